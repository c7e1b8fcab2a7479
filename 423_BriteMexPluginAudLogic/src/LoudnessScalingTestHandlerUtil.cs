/*
 * Orders a list of frequencies for a test run. GetStartIndex picks the first entry that is not
 * below the current frequency. The list is then taken upward from that entry to its end, and
 * afterwards downward from just below it to the first entry. A count mismatch is reported through
 * OdsTrace.
 */
using BriteMex.Diagnostics;
using System.Collections.Generic;

namespace BriteMex.Plugin.Aud.Logic
{
    public static class LoudnessScalingTestHandlerUtil
    {
        public static List<int> GetOrderedFrequencies(
            List<int> frequencies,
            int currentFrequency)
        {
            var orderedFrequencies = new List<int>();

            var index = GetStartIndex(frequencies, currentFrequency);
            var startIndex = index;
            var isIncreasing = false;

            // For [250, 500, 1000, 2000] and current 700, the start is 2, giving 1000 and 2000;
            // index then jumps to 1, giving 500 and 250, and the loop ends at -1.
            while (index >= 0)
            {
                orderedFrequencies.Add(frequencies[index]);

                if (!isIncreasing)
                {
                    index++;
                }
                else
                {
                    index--;
                }

                if (index == frequencies.Count)
                {
                    index = startIndex - 1;
                    isIncreasing = true;
                }
            }

            if (frequencies.Count != orderedFrequencies.Count)
            {
                var message =
                    $"Sorting has changed the number of frequencies from" +
                    $" {frequencies.Count} to {orderedFrequencies.Count}";
                OdsTrace.Instance.WriteErrorAndFail(message);
            }

            return orderedFrequencies;
        }

        private static int GetStartIndex(List<int> frequencies, int currentFrequency)
        {
            int index;
            for (index = 0;
                index < frequencies.Count && currentFrequency > frequencies[index];
                ++index)
            {
            }

            // A current frequency above every entry leaves index at Count, so the walk starts at
            // 0.
            return (index <= (frequencies.Count - 1)) ? index : 0;
        }
    }
}
