/*
 * Pairs a Bekesy test data object with a sorted list of tone audiograms. A new instance starts
 * with empty Bekesy data and two threshold tone audiograms, one for signal output Right and one
 * for Left, each keyed by its own MeasCond.
 */
using BriteMex.Data.Audiogram.AudCommon;

namespace BriteMex.Plugin.Aud.Logic
{
    /// <summary>
    /// First applied in 4.90
    /// </summary>
    internal class BekesyAndToneCurves : System.ICloneable
    {
        public BekesyAndToneCurves()
        {
            BekesyData = new BekesyTestData();
            ToneAudiograms = new ToneAudiogramSortedList();
            ToneAudiogramData left = new ToneAudiogramData(ToneMeasurementType.Threshold, TSignalOutput.Right);
            ToneAudiogramData right = new ToneAudiogramData(ToneMeasurementType.Threshold, TSignalOutput.Left);
            ToneAudiograms.Add(left.MeasCond, left);
            ToneAudiograms.Add(right.MeasCond, right);
        }

        public BekesyTestData BekesyData { get; set; }
        public ToneAudiogramSortedList ToneAudiograms { get; set; }

        public object Clone()
        {
            // The object initializer runs after the constructor, so the two seeded default
            // audiograms are replaced by the clones of this instance's members.
            return new BekesyAndToneCurves
            {
                BekesyData = (BekesyTestData)BekesyData.Clone(),
                ToneAudiograms = (ToneAudiogramSortedList)ToneAudiograms.Clone()
            };
        }
    }
}
