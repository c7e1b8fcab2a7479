namespace BriteMex.Plugin.Aud.Logic
{
    /// <summary>
    /// Represents a single test point that shall be included in the loudness scaling test.
    /// The testpoint is given as a combitation of a frequency vs. a level.
    /// </summary>
    internal struct TestPoint
    {
        public short Frequency { get; set; }

        public short Level { get; set; }

        public TestPoint(
            int frequency,
            int level)
            : this()
        {
            // Values outside the short range are truncated by the cast, not rejected.
            this.Frequency = (short)frequency;
            this.Level = (short)level;
        }
    }
}
