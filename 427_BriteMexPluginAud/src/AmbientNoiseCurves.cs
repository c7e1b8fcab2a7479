namespace BriteMex.Plugin.Aud
{
    // the ambient noise curves that the MPANL handler (423) computes and the processes (432) show

    /// <summary>
    /// The maximum permissible ambient noise level per third-octave band (dB), one value per
    /// center frequency of <see cref="AmbientNoiseBaseCurve"/>; NaN marks a band without a limit.
    /// </summary>
    public class AmbientNoiseLevelCurve : AmbientNoiseBaseCurve
    {
        private readonly double[] _curve;

        public AmbientNoiseLevelCurve()
        {
            _curve = new double[Length];
            for (int ix = 0; ix < _curve.Length; ix++)
                _curve[ix] = double.NaN;
        }

        /// <summary>A copy of the given band values; there must be one per center frequency.</summary>
        public AmbientNoiseLevelCurve(double[] initialValue)
        {
            if (initialValue.Length != Length)
                throw new System.ArgumentException("Wrong length of initialValue");
            _curve = (double[])initialValue.Clone();
        }

        public double this[int ix]
        {
            get { return _curve[ix]; }
            set { _curve[ix] = value; }
        }

        public double this[Index ix]
        {
            get { return _curve[(int)ix]; }
            set { _curve[(int)ix] = value; }
        }
    }

    /// <summary>
    /// The measured ambient noise per band with its status against the permissible level.
    /// </summary>
    public class AmbientNoiseStatusCurve : AmbientNoiseCurve<Status>
    {
        public AmbientNoiseStatusCurve()
        {
        }

        /// <summary>
        /// The worst band status (Error over Warning over OK); Unknown when no band has a status.
        /// </summary>
        public virtual Status OverallStatus
        {
            get
            {
                Status overall = Status.Unknown;
                for (int ix = 0; ix < Length; ix++)
                {
                    if (this[ix] != null && this[ix].Item2 > overall)
                        overall = this[ix].Item2;
                }
                return overall;
            }
        }
    }
}
