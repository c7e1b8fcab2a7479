namespace BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling
{
    /// <summary>
    /// VSM Vector memory status.
    /// </summary>
    public class MemoryStatus
    {
        private int free;
        private int freeMin;
        private int freeMax;

        /// <summary>
        /// Constructor for MemoryStatus.
        /// </summary>
        /// <param name="free">Actual free memory (doesn't include memory reserved for stack).</param>
        /// <param name="freeMin">Min free memory.</param>
        /// <param name="freeMax">Max free memory.</param>
        public MemoryStatus(int free, int freeMin, int freeMax)
        {
            this.free = free;
            this.freeMin = freeMin;
            this.freeMax = freeMax;
        }

        /// <summary>
        /// Actual free memory (doesn't include memory reserved for stack).
        /// </summary>
        public int Free
        {
            get { return free; }
        }

        /// <summary>
        /// Min free memory.
        /// </summary>
        public int FreeMin
        {
            get { return freeMin; }
        }

        /// <summary>
        /// Max free memory.
        /// </summary>
        public int FreeMax
        {
            get { return freeMax; }
        }
    }
}
