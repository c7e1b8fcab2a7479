using System;

namespace BriteMex.Plugin.Aud.Logic
{
  /// <summary>
  /// The AMA (CPT) monaural hearing impairment of an air conduction audiogram: the mean threshold
  /// at 500, 1000, 2000 and 3000 Hz less a 25 dB low fence, 1.5 % per dB, limited to 0-100 %.
  /// Thresholds are in tenths of a dB, as stored; without a normal threshold at one of the four
  /// frequencies there is no result (NA).
  /// </summary>
  public static class CptAmaCalculation
  {
    private const int NA = -32767;
    private static readonly int[] Frequencies = { 500, 1000, 2000, 3000 };
    private const double LowFence = 250;        // 25 dB in tenths
    private const double PercentPerTenth = 0.15; // 1.5 % per dB

    public static int Calculate(IToneAudiogram toneAudiogram)
    {
      double sum = 0;
      foreach (int freq in Frequencies)
      {
        int value = FindValueAtFreq(toneAudiogram, freq);
        if (value == NA)
          return NA;
        sum += value;
      }

      double impairment = (sum / Frequencies.Length - LowFence) * PercentPerTenth;
      return (int)Math.Round(Math.Max(0, Math.Min(100, impairment)), MidpointRounding.AwayFromZero);
    }

    private static int FindValueAtFreq(IToneAudiogram toneAudiogram, int freq)
    {
      foreach (ITonePoint tPoint in toneAudiogram.Curve)
      {
        if (tPoint.Freq1 == freq && tPoint.Intensity1 != NA &&
            tPoint.Status == BriteMex.Data.Audiogram.AudCommon.TPointStatus.Normal)
        {
          return tPoint.Intensity1;
        }
      }
      return NA;
    }
  }
}
