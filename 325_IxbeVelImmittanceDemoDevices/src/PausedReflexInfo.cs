namespace IxbeVel.Immittance.DemoDevices
{
    internal struct PausedReflexInfo
    {
        internal readonly double Level;
        /// <summary>
        /// A nullable three-way direction, so default(PausedReflexInfo) holds level zero and "equal
        /// to".
        /// </summary>
        internal readonly bool? TurnItUp;            // true = greater than, false = less than, null = equal to

        public PausedReflexInfo(double level, bool? turnItUp)
        {
            Level = level;
            TurnItUp = turnItUp;
        }
    }
}
