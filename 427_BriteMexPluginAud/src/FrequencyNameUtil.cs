/*
 * Holds tables of test frequencies in hertz with parallel label tables, and turns a frequency from
 * the Normal table into its short label. Each label array must stay index-aligned with its number
 * array, because lookup finds a position in Normal and reads the same position in NormalText. For
 * example, Normal[5] = 1500 pairs with NormalText[5] = "1.5k". Only the Normal table has a lookup
 * method.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BriteMex.LowLevelUtility;

namespace BriteMex.Plugin.Aud
{
    public static class FrequencyNameUtil
    {
        //---------------------------------------------------------------------
        // Define the different frequency lists as constant shorts and strings
        //---------------------------------------------------------------------        
        public static readonly short[] Normal = new short[] {
                                  125,   250, 500,   750, 
										1000, 1500, 2000, 
										3000, 4000, 6000, 
										8000 };

        public static readonly string[] NormalText = new string[] {
                                  "125", "250", "500", "750", 
                                  "1k", "1.5k", "2k", "3k", 
                                  "4k", "6k", "8k"
                                  };

        /// <summary>
        /// Starts at 8000, the last value of Normal, so the two ranges share one frequency.
        /// </summary>
        public static readonly short[] High = new short[] 
        {
            8000, 9000, 10000, 
		    11200, 12500, 14000, 
		    16000, 18000, 20000
        };

        public static readonly string[] HighText = new string[]
        {
            "8k", "9k", "10k", 
		    "11.2k", "12.5k", "14k", 
		    "16k", "18k", "20k"
        };

        /// <summary>
        /// Same as Normal with 12500 appended; FullText likewise gains "12.5k" at the end.
        /// </summary>
        public static readonly short[] Full = new short[]
        {
            125,   250, 500,   750,
            1000, 1500, 2000,
            3000, 4000, 6000,
            8000, 12500
        };

        public static readonly string[] FullText = new string[]
        {
            "125", "250", "500", "750",
            "1k", "1.5k", "2k", 
            "3k", "4k", "6k",
            "8k", "12.5k"
        };

        //---------------------------------------------------------------------
        // Methods to get a string from the frequency depending on the type of list
        //---------------------------------------------------------------------        
        static int? NormalFrequency2Index(short frequency)
        {
            // The matches are turned into a list once, so Any and Single below read the same
            // result without running the search again.
            IEnumerable<int> index = Normal.IndexesWhere(
                freq => freq == frequency).ToList();

            if (!index.Any())
            {
                return null;
            }
            // Single throws on more than one match; Normal has no repeated values, so a found
            // match is unique.
            return index.Single();
        }

        /// <summary>
        /// Example: 1500 finds index 5 and returns "1.5k". 9000 or 12500 are not in Normal, so they
        /// give null rather than a label.
        /// </summary>
        public static string GetStringFromNormal(short frequency)
        {
            int? index = NormalFrequency2Index(frequency);
            if (!index.HasValue)
            {
                return null;
            }

            return NormalText[index.Value];
        }
    }
}
