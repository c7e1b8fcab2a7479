/*
 * Supplies three frequency axes, each made of a values array and a label array of the same length
 * with matching indexes.
 */
namespace BriteMex.Plugin.Aud
{
    public static class MaskingTableFrequencies
    {
        /// <summary>
        /// Eleven entries; NormalLabels[4] is 1k for 1000, so editing one array means editing its
        /// partner too.
        /// </summary>
        public static short[] NormalValues = new short[]
        {
            125,  250, 500,
            750, 1000,  1500,
            2000, 3000, 4000,
            6000, 8000
        };

        public static string[] NormalLabels = new string[]
        {
            "125",  "250", "500", "750", "1k", "1.5k", "2k", "3k", "4k", "6k", "8k"
        };

        /// <summary>
        /// Nine entries, starting at 8000, the last Normal value, and running to 20000.
        /// </summary>
        public static short[] ZoomedHighValues = new short[]
        {
            8000,  9000,  10000,
            11200, 12500, 14000, 
            16000, 18000, 20000
        };

        public static string[] ZoomedHighLabels = new string[]
        {
            "8k",   "9k",   "10k",
            "11.2k", "12.5k", "14k", 
            "16k", "18k", "20k"
        };

        /// <summary>
        /// The Normal list with 12500 appended, for twelve entries.
        /// </summary>
        public static short[] FullValues = new short[]
        {
            125,   250,  500,
            750,   1000, 1500,
            2000,  3000, 4000,
            6000,  8000, 12500
        };
        public static string[] FullLabels = new string[]
        {
            "125",  "250", "500", "750", "1k", "1.5k",  "2k",  "3k",  "4k",  "6k",  "8k", "12.5k"
        };
    }
}
