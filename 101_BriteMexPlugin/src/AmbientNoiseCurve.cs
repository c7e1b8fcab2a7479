namespace BriteMex.Plugin
{
    /// <summary>
    /// The measured ambient noise curve
    /// </summary>
    public class MeasuredAmbientNoiseCurve: AmbientNoiseCurve<MeasuredAmbientNoiseStatus>
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MeasuredAmbientNoiseCurve"/> class.
        /// </summary>
        public MeasuredAmbientNoiseCurve()
        {
        }

        #endregion
    }

    /// <summary>
    /// Common for the level curves (Ambient Noise and Stimulus)
    /// </summary>
    public class AmbientNoiseCurve<T>: AmbientNoiseBaseCurve
    {
        #region Fields

        /// <summary>
        /// The curve
        /// </summary>
        [System.CLSCompliant(false)]
        protected System.Tuple<double, T>[] _curve;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AmbientNoiseCurve{T}"/> class.
        /// </summary>
        /// <param name="initialValue">The initial values.</param>
        public AmbientNoiseCurve(System.Tuple<double, T>[] initialValue)
        {
            // initialValue must hold exactly Length (25) points, one per center frequency. A null
            // array throws NullReferenceException here.
            if (initialValue.Length != Length)
                throw new System.ArgumentException("Wrong length of initialValue");

            // A new array is built, so later writes to initialValue's slots do not reach this
            // curve. The tuples themselves are shared, but a Tuple cannot be changed.
            _curve = new System.Tuple<double, T>[Length];
            for (int ix = 0; ix < Length; ix++)
                _curve[ix] = initialValue[ix];
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AmbientNoiseCurve{T}"/> class.
        /// </summary>
        public AmbientNoiseCurve()
        {
            _curve = new System.Tuple<double, T>[Length];
            for (int ix = 0; ix < _curve.Length; ix++)
            {
                // NaN in Item1 marks a band with no value, and GetMaxPoint treats such a point as
                // absent.
                _curve[ix] = new System.Tuple<double, T>(System.Double.NaN, default(T));
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets index element.
        /// </summary>
        /// <value>
        /// The <see cref="System.Tuple"/>.
        /// </value>
        public System.Tuple<double, T> this[int ix]
        {
            get { return _curve[ix]; }
            set { _curve[ix] = value; }
        }

        /// <summary>
        /// Gets or sets index element.
        /// </summary>
        /// <value>
        /// The <see cref="System.Tuple"/>.
        /// </value>
        /// <param name="ix">The index.</param>
        public System.Tuple<double, T> this[Index ix]
        {
            // The enum value is used directly as the array position, so Index must stay in the
            // same order as the frequency table.
            get { return _curve[(int)ix]; }
            set { _curve[(int)ix] = value; }
        }

        #endregion

        #region Public methods
        /// <summary>
        /// Gets the point with the maximum below-level value.
        /// </summary>
        /// <param name="pointA">The point A.</param>
        /// <param name="pointB">The point B.</param>
        /// <returns>The point with the maximum below-level value</returns>
        public static System.Tuple<double, T> GetMaxPoint(System.Tuple<double, T> pointA, System.Tuple<double, T> pointB)
        {
            // NaN counts as missing, so the other point wins. If both are NaN, pointB (also NaN)
            // is returned.
            if (System.Double.IsNaN(pointA.Item1))
                return pointB;
            if (System.Double.IsNaN(pointB.Item1))
                return pointA;

            // Ties go to pointB. Example: (42.0, a) and (42.0, b) gives (42.0, b), and (50.0, a)
            // and (NaN, b) gives (50.0, a).
            if (pointA.Item1 > pointB.Item1)
                return pointA;
            
            return pointB;
        }

        #endregion
    }

    /// <summary>
    /// Common for the level curves (Ambient Noise and Stimulus)
    /// </summary>
    public class AmbientNoiseBaseCurve
    {
        #region Fields

        /// <summary>
        /// The center frequencies
        /// </summary>
        private static readonly double[] _centerfrequencies = 
        {
            31.5, 40.0, 50.0, 63.0, 80.0, 
                100.0, 125.0, 160.0, 200.0, 250.0, 
                315.0, 400.0, 500.0, 630.0, 800.0,
                1000.0, 1250.0, 1600.0, 2000.0, 2500.0,
                3150.0, 4000.0, 5000.0, 6300.0, 8000.0,
        };

        #endregion

        #region Enums

        /// <summary>
        /// Enumeration for indexing.
        /// </summary>
        public enum Index
        {
            /// <summary>
            /// Each member's value is its position in the center-frequency table; for example,
            /// f1000 is 15 and maps to 1000.0. Add or remove members only together with that table.
            /// </summary>
            f31_5 = 0,
            f40,
            f50,
            f63,
            f80,
            f100,
            f125,
            f160,
            f200,
            f250,
            f315,
            f400,
            f500,
            f630,
            f800,
            f1000,
            f1250,
            f1600,
            f2000,
            f2500,
            f3150,
            f4000,
            f5000,
            f6300,
            f8000,
            // Names 423's MPANL tables use
            _250 = f250, _500 = f500,
        };
        #endregion

        #region Static properties

        /// <summary>
        /// Gets the center frequencies.
        /// </summary>
        /// <value>The center frequencies.</value>
        public static double[] Centerfrequencies
        {
            // Returns the shared static array, not a copy. A change made through it affects every
            // curve and every Centerfrequency lookup.
            get { return _centerfrequencies; }
        }

        /// <summary>
        /// Gets the center frequency.
        /// </summary>
        /// <param name="ix">The index.</param>
        /// <returns></returns>
        public static double Centerfrequency(Index ix)
        {
            return _centerfrequencies[(int)ix];
        }

        /// <summary>
        /// Gets the center frequency.
        /// </summary>
        /// <param name="ix">The index.</param>
        /// <returns></returns>
        public static double Centerfrequency(int ix)
        {
            // Valid ix runs from 0 to 24. Any other value throws IndexOutOfRangeException.
            return _centerfrequencies[ix];
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the length.
        /// </summary>
        /// <value>
        /// The length.
        /// </value>
        public int Length
        {
            // An instance property over static data, so every curve has the same length, 25.
            get { return _centerfrequencies.Length; }
        }
        #endregion
    }
}
