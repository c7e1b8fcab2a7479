/*
 * Shares one lazily extended prime list and scans it from index 0 for the first prime not less
 * than n, so n = 7 gives 7 and n = 8 gives 11.
 */
namespace NorsaVel.NumLib
{
    using System.Collections.Generic;

    public static class PrimeUtil
    {
        public static readonly IReadOnlyList<int> Primes = new PrimeList();

        public static int FirstPrimeAbove(double n)
        {
            int index = FirstPrimeIndexAbove(n);
            return Primes[index];
        }

        public static int FirstPrimeIndexAbove(double n)
        {
            int index = 0;
            while (Primes[index] < n)
            { index++; }
            return index;
        }
    }
}
