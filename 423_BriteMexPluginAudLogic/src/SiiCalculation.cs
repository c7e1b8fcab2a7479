using System;

namespace BriteMex.Plugin.Aud.Logic
{
  /// <summary>
  /// Support for calculating a speech intelligibility index.
  /// </summary>
  public static class SiiCalculation
  {
    /// <summary>
    /// Marker for a missing intensity; Calculate returns it when the curve lacks the needed
    /// frequencies.
    /// </summary>
    private const int NA = -32767;

    /// <summary>
    /// Returns the first point at exactly this frequency with a usable intensity and Normal or
    /// PresentButAbsent status, else NA.
    /// </summary>
    private static int FindValueAtFreq(IToneAudiogram toneAudiogram, int freq)
    {
      foreach (ITonePoint tPoint in toneAudiogram.Curve)
      {
        if (tPoint.Freq1 == freq)
        {
          if (tPoint.Intensity1 != NA)
          {
            if (tPoint.Status == BriteMex.Data.Audiogram.AudCommon.TPointStatus.Normal ||
              tPoint.Status == BriteMex.Data.Audiogram.AudCommon.TPointStatus.PresentButAbsent)
            {
              return tPoint.Intensity1;
            }
          }
        }
      }
      return NA;
    }

    // this array conforms to:
    // ANSI S3.5-1997 Speech Intelligibility Index (Table 3)
    // NOTE: Aid gain in original table is substracted from curve and added back in, thus ignoring it here.
    // NOTE: We use 315 instead of 316, hence error in DI for this frequency at 316, 398, 501 Hz =396 * log10(f/316)
    // NOTE: We use 100 instead of 101, hence error in DI for this frequency at 5010, 6310, 7940, 10000 Hz = 364.45 * -log10(f/5010)
    private static int[] FreqThirdOctHL = { 200, 250, 315, 400, 500, 630, 750, 1000, 1250, 1500, 2000, 2500, 3000, 4000, 5000, 6000, 8000 };
    /// <summary>
    /// Dots per band, parallel to FreqThirdOctHL; all three arrays must keep the same length and
    /// order.
    /// </summary>
    private static int[] AIdotCount = { 1, 2, 3, 4, 6, 6, 7, 8, 9, 9, 9, 9, 8, 8, 5, 4, 2 };
    private static int[] AIvaHL = { 420, 400, 433, 467, 500, 500, 500, 500, 500, 500, 500, 500, 500, 467, 433, 400, 350 };
    /// <summary>
    /// Returns the position of freq in FreqThirdOctHL, or -1 when freq is not a table frequency.
    /// </summary>
    private static int Freq2Index(int freq)
    {
      int ret = -1;
      for (int i = 0; i < FreqThirdOctHL.GetLength(0); i++)
      {
        if (FreqThirdOctHL[i] == freq)
          ret = i;
      }
      return ret;
    }

    /// <summary>
    /// Interpolates on table index rather than frequency, using usable points whose frequency is in
    /// the table. Assumes the curve is sorted by frequency, since the last lower point wins and the
    /// first higher one stops the loop.
    /// </summary>
    private static int FindInterpolatedValueAtFreq(IToneAudiogram toneAudiogram, int freq, int findex)
    {
      int hiVal = NA;
      int loVal = NA;
      int hiFindex = -1;
      int loFindex = -1;
      float m, c;	// slope and intersect for linear interpolation between lo & hi.

      foreach (ITonePoint tPoint in toneAudiogram.Curve)
      {
        if (tPoint.Intensity1 != NA)
        {
          if (tPoint.Status == BriteMex.Data.Audiogram.AudCommon.TPointStatus.Normal ||
            tPoint.Status == BriteMex.Data.Audiogram.AudCommon.TPointStatus.PresentButAbsent)
          {
            if (tPoint.Freq1 < freq)
            {
              int freqIndex = Freq2Index(tPoint.Freq1);
              if (freqIndex != -1)
              {
                loVal = tPoint.Intensity1;
                loFindex = freqIndex;
              }
            }
            if (tPoint.Freq1 == freq)
              return tPoint.Intensity1;
            if (tPoint.Freq1 > freq)
            {
              hiVal = tPoint.Intensity1;
              hiFindex = Freq2Index(tPoint.Freq1);
              if (hiFindex != -1)
              {
                break;
              }
            }
          }
        }
      }
      // With a neighbour on one side only, that value is used flat; with none, NA.
      if (loFindex == -1 || hiFindex == -1)
      {
        if (loFindex != -1)
          return loVal;
        if (hiFindex != -1)
          return hiVal;
        return NA;
      }
      // We know hi,low is above and below a valid freq
      m = (float)(hiVal - loVal) / (float)(hiFindex - loFindex);
      c = loVal - m * loFindex;
      return (int)(m * findex + c);
    }
    /// <summary>
    /// Calculates the speech intelligibility of the given tone audiogram
    /// </summary>
    /// <param name="toneAudiogram"></param>
    /// <returns></returns>
    public static int Calculate(IToneAudiogram toneAudiogram)
    {
      int siiCount = 0;
      if (FindValueAtFreq(toneAudiogram, 250) == NA)
        return NA;

      if (FindValueAtFreq(toneAudiogram, 6000) == NA &&
        FindValueAtFreq(toneAudiogram, 6300) == NA)
        return NA;

      for (int i = 0; i < FreqThirdOctHL.GetLength(0); i++)
      {
        int curVal = FindInterpolatedValueAtFreq(toneAudiogram, FreqThirdOctHL[i], i);
        if (curVal == NA)
          throw new System.Exception("FindInterpolatedValueAtFreq failed");

        // For each dot...
        for (int j = 0; j < AIdotCount[i]; j++)
        {
          // Dots are spread evenly over 300 tenths below the band top. Example: top 500 with 6
          // dots gives 475, 425, ... 225.
          int LPt = (int)((double)AIvaHL[i] - ((double)j + 0.5d) * 300d / (double)AIdotCount[i]);
          // LPt is now at the bottom of the dot
          if (curVal < LPt)
            siiCount++;
        }
      }
      return siiCount;
    }
  }
}
