/*
 * Holds the lower and upper edge frequencies of one band for the range tables, set at
 * construction.
 */
namespace IxbeVel.Pmm.CommonPresentation.Utility
{
    public class CrossFrequencies
    {
        internal CrossFrequencies(int lower, int higher)
        {
            Lower = lower;
            Higher = higher;
        }

        public int Higher { get; private set; }

        public int Lower { get; private set; }
    }
}
