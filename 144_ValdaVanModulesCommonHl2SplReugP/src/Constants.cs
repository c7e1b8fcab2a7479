/*
 * Holds shared integer tables and the sentinel for undefined integer levels. One table is built
 * lazily on first read; the other is a fixed ascending list of 24 frequency values.
 */
namespace ValdaVan.Modules.Common.Hl2Spl.ReugPredicter
{
    public static class Constants
    {
        private static int[] iso_389_7 = null;

        public const int UndefInt32 = -32767;

        public static int[] Iso_389_7
        {
            get
            {
                // The array is built on the first read and then kept, so every caller gets the
                // same instance and a write through it is seen by all.
                if (iso_389_7 == null)
                {
                    iso_389_7 = new int[] { 227, 110, 38, 20, 26, -4, -15, -56, -72, 28, 113 };
                }
                return iso_389_7;
            }
        }

        public static readonly int[] ansiFrequencies = { 
            125, 160, 200, 250, 315, 400, 500, 630, 750, 800, 1000, 1250, 1500, 1600,
            2000, 2500, 3000, 3150, 4000, 5000, 6000, 6300, 8000, 10000,
        };
    }
}
