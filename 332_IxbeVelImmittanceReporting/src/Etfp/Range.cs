/*
 * Serializable pair of integer bounds. The parameterless constructor leaves both at zero, and
 * nothing checks that the lower bound is at most the upper bound.
 */
using System;

namespace IxbeVel.Immittance.Reporting.Etfp
{
    [Serializable]
    public class Range
    {
        public int LowerBound { get; set; }
        public int UpperBound { get; set; }

        public Range(int lowerBound, int upperBound)
        {
            LowerBound = lowerBound;
            UpperBound = upperBound;
        }

        public Range()
        {
        }
    }
}
