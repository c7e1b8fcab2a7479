namespace IxbeVel.Pmm.CommonPresentation.Interface
{
    /// <summary>
    /// One point of a Pmm curve: frequency in Hz and level in dB. A value type, so a default point
    /// (frequency 0) marks "not found".
    /// </summary>
    public struct CurvePoint
    {
        public CurvePoint(double frequency, double level)
        {
            Frequency = frequency;
            Level = level;
        }

        public double Frequency { get; }

        public double Level { get; }
    }
}
