/*
 * Defines CBCurve, a curve of integer points where SharedConstants.UndefInt16 marks an undefined
 * band, and Curve, which pairs a CBCurve with a CurveTypes.Resolution. CBCurve reads and writes
 * points through its base indexer, either by plain index or by a CurveTypes.R11, R21 or R161 enum
 * value. For the enum forms it first checks that the curve length matches that resolution. The
 * Enum-typed indexer picks the matching typed indexer from the value's runtime type. Curve sizes
 * its CBCurve from the resolution, can fill every band with one value, and clones by copying
 * itself and then cloning the CBCurve.
 */
namespace BriteMex.Modules.FftCurve.Interface
{
    using System;
    using BriteMex.Modules.FftCurve.Interface.CurveType;

    public class CBCurve : FftCurve, ICloneable 
    {
        /// <summary>The value of an undefined band (the REM Noah converters (075) test for it).</summary>
        public const short NullCurveValue = SharedConstants.UndefInt16;

        /// <summary>
        /// New points start undefined rather than zero, so Max, Min and IsEmpty treat a fresh curve
        /// as having no values.
        /// </summary>
        public CBCurve(int resolution) : base(resolution) 
        {
            for(int i = 0; i < resolution; i++)
            {
                this.fftpoints[i] = SharedConstants.UndefInt16;	
            }
        }

        public CBCurve(int[] array) : base(array) 
        {
        }

        public int Max
        {
            get 
            {
                // Starts at the undefined marker and takes the first defined point as seed; e.g.
                // points {-32767, 5, 12} give 12, and a curve with no defined point returns
                // -32767.
                int maxValue = SharedConstants.UndefInt16;
				
                for(int i = 0; i < this.fftpoints.Length; i++) 
                {
                    if(this.fftpoints[i] != SharedConstants.UndefInt16)
                    {
                        maxValue = (maxValue == SharedConstants.UndefInt16) ? this.fftpoints[i] : Math.Max(this.fftpoints[i], maxValue);
                    }
                }

                return maxValue;
            }
        }

        public int Min
        {
            get 
            {
                // Mirrors Max: {-32767, 5, 12} gives 5, and an all-undefined curve gives -32767; a
                // stored -32767 is always skipped as undefined.
                int minValue = SharedConstants.UndefInt16;

                for (int i = 0; i < this.fftpoints.Length; i++) 
                {
                    if (this.fftpoints[i] != SharedConstants.UndefInt16) 
                    {
                        minValue = (minValue == SharedConstants.UndefInt16) ? this.fftpoints[i] : Math.Min(this.fftpoints[i], minValue);
					}
				}

                return minValue;
            }
        }

        internal CBCurve(CBCurve initialObject) : base((FftCurve)initialObject) 
        {
            
        }
		
        /// <summary>
        /// Hides the base indexer with accessors that forward to it through GetValue and SetValue,
        /// so range checks and side effects are those of the base indexer.
        /// </summary>
        public int this[int index]
        {
            get 
            {
                return this.GetValue(index);
            }
            set 
            {
                this.SetValue(index, value);
            }
        }

        private int GetValue(int index)
        {
            return base[index];
        }

        private void SetValue(int index, int value)
        {
            base[index] = value;
        }

        public int this[CurveTypes.R11 index] 
        {
            get
            {
                // Throws ArgumentException when the curve length differs from the R11 length given
                // by CurveTypes.R2Length, before the enum value is used as an array index.
                if (this.FftPoints.Length != CurveTypes.R2Length(CurveTypes.Resolution.R11)) 
                {
                    throw new ArgumentException("This curve is not an R11");
                }
                return this.GetValue((int)index);
            }
            set
            {
                if (this.FftPoints.Length != CurveTypes.R2Length(CurveTypes.Resolution.R11)) {
                    throw new ArgumentException("This curve is not an R11");
                }
                this.SetValue((int)index, value);
            }
        }

        /// <summary>
        /// Same length check as the R11 indexer, against the R21 length.
        /// </summary>
        public int this[CurveTypes.R21 index] 
        {
            get 
            {
                if (this.FftPoints.Length != CurveTypes.R2Length(CurveTypes.Resolution.R21))
                {
                    throw new ArgumentException("This curve is not an R21");
                }
                return this.GetValue((int)index);
            }
            set 
            {
                if (this.FftPoints.Length != CurveTypes.R2Length(CurveTypes.Resolution.R21)) 
                {
                    throw new ArgumentException("This curve is not an R21");
                }
                this.SetValue((int)index, value);
            }
        }

        /// <summary>
        /// Same length check as the R11 indexer, against the R161 length.
        /// </summary>
        public int this[CurveTypes.R161 index]
        {
            get
            {
                if (this.FftPoints.Length != CurveTypes.R2Length(CurveTypes.Resolution.R161)) 
                {
                    throw new ArgumentException("This curve is not an R161");
                }
                return this.GetValue((int)index);
            }
            set
            {
                if (this.FftPoints.Length != CurveTypes.R2Length(CurveTypes.Resolution.R161)) {
                    throw new ArgumentException("This curve is not an R161");
                }
                this.SetValue((int)index, value);
            }
        }

        /// <summary>
        /// Dispatches on the exact runtime type of index to one of the three typed indexers, each
        /// of which then checks the curve length; an enum of any other type throws
        /// ArgumentException, and a null index throws at GetType.
        /// </summary>
        public int this[Enum index] 
        {
            get 
            {
                Type enumType = index.GetType();
                if (enumType == typeof(CurveTypes.R11))
                {
                    return this[(CurveTypes.R11)index];
                } 
                else if (enumType == typeof(CurveTypes.R21))
                {
                    return this[(CurveTypes.R21)index];
                } 
                else if (enumType == typeof(CurveTypes.R161))
                {
                    return this[(CurveTypes.R161)index];
                }
                throw new ArgumentException("Point must be either R11, R21 or R161");
            }
            set 
            {
                Type enumType = index.GetType();
                if (enumType == typeof(CurveTypes.R11))
                {
                    this[(CurveTypes.R11)index] = value;
                } 
                else if (enumType == typeof(CurveTypes.R21)) 
                {
                    this[(CurveTypes.R21)index] = value;
                } 
                else if (enumType == typeof(CurveTypes.R161)) 
                {
                    this[(CurveTypes.R161)index] = value;
                } 
                else 
                {
                    throw new ArgumentException("Point must be either R11, R21 or R161");
                }
            }
        }

        /// <summary>
        /// Copies through the internal CBCurve(CBCurve) constructor, which hands this curve to the
        /// FftCurve base constructor.
        /// </summary>
        public override object Clone() 
        {
            return new CBCurve(this);
        }

        /// <summary>
        /// A zero-length curve counts as empty; otherwise the curve is empty only when every point
        /// equals one of the undefined markers, so a single defined point returns false.
        /// </summary>
        public bool IsEmpty
        {
            get {
                if (this.fftpoints.Length == 0) 
                {
                    return true;
                }

                for (int i = 0; i < this.fftpoints.Length; i++) {
                    if ((this.fftpoints[i] != SharedConstants.UndefInt16)
                        && (this.fftpoints[i] != SharedConstants.UndefInt32)) 
                    {
                        return false;
                    }
                }

                return true;
            }
        }
    }

    public class Curve
    {
        /// <summary>The value of an undefined band (the REM Noah converters (075) test for it).</summary>
        public const short NullCurveValue = SharedConstants.UndefInt16;

        /// <summary>
        /// Set from the constructor argument or derived from the curve length; the Resolution
        /// setter changes it without resizing cb.
        /// </summary>
        private CurveTypes.Resolution resolution;

        private CBCurve cb;
        /// <summary>
        /// Replacing the CBCurve leaves resolution as it was.
        /// </summary>
        public CBCurve cB
        {
            get
            {
                return this.cb;
            }
            set
            {
                this.cb = value;
            }
        }

        public CurveTypes.Resolution Resolution
        {
            get
            {
                return this.resolution;
            }
            set
            {
                this.resolution = value;
            }
        }

        public Curve(CurveTypes.Resolution resolution)
        {
            this.Resolution = resolution;
            // The point count comes from CurveTypes.R2Length for the resolution, and every point
            // starts at the undefined marker set by the CBCurve constructor.
            this.cb = new CBCurve(CurveTypes.R2Length(resolution));
        }

        public Curve(CurveTypes.Resolution resolution, int initial_cB)
        {
            this.Resolution = resolution;
            this.cb = new CBCurve(CurveTypes.R2Length(resolution));

            // Walks every value of the enum type that CurveTypes.R2Type gives for this resolution
            // and writes initial_cB through the Enum indexer, which checks the curve length
            // against that resolution.
            foreach (Enum index in Enum.GetValues(CurveTypes.R2Type(resolution))) 
            {
                this.cb[index] = initial_cB;
            }
        }

        public Curve(CBCurve initial_cB)
        {
            // Resolution is derived from the given curve's length through CurveTypes.Length2R, and
            // the CBCurve is kept by reference, not copied.
            this.resolution = CurveTypes.Length2R(initial_cB.Length);
            this.cb = initial_cB;
        }

        public void Clear(int undefined_cB)
        {
            // Delegates to the CBCurve's ClearCurve with the given fill value.
            this.cb.ClearCurve(undefined_cB);
        }

        public Curve Clone()
        {
            // MemberwiseClone copies resolution and the cb reference; the next line swaps in a
            // cloned CBCurve so the copy does not share this curve's CBCurve instance.
            Curve curve = (Curve)this.MemberwiseClone();
            curve.cB = (CBCurve)this.cB.Clone();
            return curve;
        }
    }


}
