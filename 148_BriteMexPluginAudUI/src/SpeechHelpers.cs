/*
 * Formats speech-test scores and word counts for display, with the NotAvailable sentinel marking a
 * missing value.
 */
namespace BriteMex.Plugin.Aud.UI
{
    using System;
    using System.Globalization;
    using BriteMex.Plugin.Aud;

    public static class SpeechHelpers
    {
        private const int NotAvailable = -32767;

        public static string SpeechScoreToString(int score)
        {
            // A missing score is shown as 0.0; otherwise, e.g., 8550 gives "85.5" in the installed
            // UI culture.
            return SpeechScoreToPercentage(score == NotAvailable ? 0 : score)
                .ToString("F1", CultureInfo.InstalledUICulture);
        }

        public static double SpeechScoreToPercentage(double score)
        {
            // Score is in hundredths: 8556 / 100 = 85.56, rounded to 85.6.
            return Math.Round((double)(score / 100), 1);
        }

        public static string SpeechCountToString(
            int words, 
            int currentWordCount, 
            int totalWordCount, 
            WordCounterMode wordCounterMode, 
            ScoreCounterMode scoreCounterMode, 
            bool usingWordList,
            bool areItemsIdentified,
            bool deviceCanBeControlled)
        {
            // An unavailable current count yields an empty string.
            if (currentWordCount == NotAvailable)
            {
                return string.Empty;
            }

            // With identified items or points scoring on a controllable device, only the current
            // count is shown, e.g. "7".
            if ((areItemsIdentified || scoreCounterMode == ScoreCounterMode.Points) && deviceCanBeControlled)
            {
                return currentWordCount.ToString(CultureInfo.InvariantCulture);
            }

            string s = words.ToString(CultureInfo.InvariantCulture);

            // Denominator is the current count in points mode or with a word list, else the total,
            // e.g. 12 and 25 give "12/25"; a zero total gives "12/0".
            if (totalWordCount != 0)
            {
                if (wordCounterMode == WordCounterMode.Points || usingWordList)
                {
                    s += "/" + currentWordCount.ToString(CultureInfo.InvariantCulture);
                }
                else
                {
                    s += "/" + totalWordCount.ToString(CultureInfo.InvariantCulture);
                }
            }
            else
            {
                s += "/0";
            }

            return s;
        }
    }
}
