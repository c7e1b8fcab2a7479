/*
 * Immutable integer interval. The constructor stores both bounds as given, without ordering or
 * comparing them.
 */
namespace IxbeVel.Hit.StandardTestConfigurationModel.Interface
{
    public class Range
    {
        public int LowerBound { get; private set; }
        public int UpperBound { get; private set; }

        public Range(int lowerBound, int upperBound)
        {
            LowerBound = lowerBound;
            UpperBound = upperBound;
        }
    }
}
