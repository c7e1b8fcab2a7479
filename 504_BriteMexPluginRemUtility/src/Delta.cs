/*
 * Treats curve numbers as pairs in which an even number n and n + 1 belong together, so each
 * pair's low member is even and its high member is odd. The methods find a number's pair, partner
 * or bounds by testing its parity.
 */
using BriteMex.Modules.FftCurve.Interface;

namespace BriteMex.Plugin.Rem.Utility
{
    public static class Delta
    {
        public static bool IsEven(int number)
        {
            return ((number % 2) == 0) ? true : false;
        }

        public static int[] GetCurveIndices(int curveNumber, bool deltaView)
        {
            if (deltaView)
            {
                // In delta view, both members of the pair are returned, low first: 5 gives {4, 5},
                // and 4 also gives {4, 5}.
                return ((curveNumber % 2) == 0) ? 
                            new int[] { curveNumber, curveNumber + 1 } : 
                            new int[] { curveNumber - 1 , curveNumber };
            }
            return new int[] { curveNumber };
        }


        public static int GetPartnerId(int id)
        {
            return ((id % 2) == 0) ? id + 1 : id - 1;
        }

        public static int GetLowId(int id)
        {
            return ((id % 2) == 0) ? id : id - 1;
        }

        public static int GetHighId(int id)
        {
            return ((id % 2) == 0) ? id + 1 : id;
        }

    }
}
