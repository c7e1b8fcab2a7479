/*
 * Computes pure-tone averages from an audiogram's curve points. Calculate turns two TToneAvg flag
 * values into per-frequency weights and returns the weighted mean of the selected intensities.
 * UpdateFrequencyMultipliers builds those weights into static state and reuses them while the same
 * flag pair is passed. CalculatePtaFletcher averages the 500, 1000 and 2000 Hz points, dropping
 * the highest one when they spread too far apart. Both return null when the audiogram, its curve
 * or any needed point is missing or unusable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BriteMex.Data.Audiogram.AudCommon;

namespace BriteMex.Plugin.Aud.Logic
{
  public static class PtaCalculation
  {
    /// <summary>
    /// Maps each positive TToneAvgFrequencies value to a weight of 0, 1 or 2; shared by all calls
    /// and rebuilt only when the flag pair changes.
    /// </summary>
    static readonly SortedList<int, int> FrequencyMultipliers = new SortedList<int, int>();
    /// <summary>
    /// The flag pair the current weights were built from; both start at the enum default.
    /// </summary>
    static TToneAvg _refValue1 = default(TToneAvg);
    static TToneAvg _refValue2 = default(TToneAvg);

    /// <summary>
    /// PTA is calculated as the weighted average of the frequencies selected by value1 and value2.
    /// if one of the frequencies undefined, PTA is NULL
    /// </summary>
    public static double? Calculate(IToneAudiogram audiogram, TToneAvg value1, TToneAvg value2)
    {
      if (audiogram == null)
      {
        return null;
      }

      if (audiogram.Curve == null)
      {
        return null;
      }

      UpdateFrequencyMultipliers(value1, value2);

      int sum = 0; 
      double sumOfValues = 0.0;

      // Empty when the frequency enum has no positive values, since only those get an entry.
      if (FrequencyMultipliers.Count == 0)
      {
        return null;
      }

      List<TToneAvgFrequencies> list =
                                      Enum.GetValues(typeof(TToneAvgFrequencies)).Cast<TToneAvgFrequencies>().
                                          ToList();

      for (int index = 0; index < list.Count; index++)
      {
        var freq = (int)list[index];
       
        if (freq <= 0)
          continue;

        // Every positive frequency was entered by UpdateFrequencyMultipliers, so this lookup finds
        // its key.
        int multiplier = FrequencyMultipliers[freq];

        if (multiplier <= 0)
          continue;

        // The weight is added before the point is checked, but any failing point returns null, so
        // a partial sum is never used.
        sum += multiplier;

        ITonePoint point;
        // Only frequencies with a positive weight must exist on the curve; unselected ones are not
        // looked up.
        if (!audiogram.CurvePoints.TryGetValue(freq, out point))
        {
          return null;
        }

        // A point counts only if it is defined, its intensity is not -32767, and its status is
        // PT_PT or PT_NO_RESPONSE.
        if (point.IsUndefined || point.Intensity1 == -32767 || 
          (point.Status != TPointStatus.PT_PT && point.Status != TPointStatus.PT_NO_RESPONSE))
        {
          return null;
        }
        sumOfValues += (multiplier * point.Intensity1);
      }

      if (sum == 0)
      {
        return null;
      }

      // Example: value1 selecting 500 and 1000 Hz and value2 selecting 1000 and 2000 Hz give
      // weights 1, 2, 1; intensities 10, 20, 30 yield (10 + 40 + 30) / 4 = 20.
      return ((double) sumOfValues/(double) sum);
    }

    static void UpdateFrequencyMultipliers(TToneAvg value1, TToneAvg value2)
    {
      if (value1 == _refValue1 && value2 == _refValue2)
      {
        return;
      }

      FrequencyMultipliers.Clear();

      List<TToneAvgFrequencies> frequencies = Enum.GetValues(typeof(TToneAvgFrequencies)).Cast<TToneAvgFrequencies>().ToList();
      List<TToneAvg> toneAvgs = Enum.GetValues(typeof(TToneAvg)).Cast<TToneAvg>().ToList();

      for (int i = 0; i < frequencies.Count; i++)
      {
        var freq = (int)frequencies[i];

        if (freq <= 0)
          continue;

        // Pairs the i-th frequency with the i-th TToneAvg value, so the two enums must list their
        // members in matching order; a frequency selected by both values weighs 2.
        int multiplier = ((value1 & toneAvgs[i]) > 0 ? 1 : 0);
        multiplier += ((value2 & toneAvgs[i]) > 0 ? 1 : 0);
        FrequencyMultipliers[freq] = multiplier;
      }

      _refValue1 = value1;
      _refValue2 = value2;
    }

    #region PTA-Fletcher

    /// <summary>
    /// Calculates and returns the "real" PTA value for a certain audiogram curve (currently only for RfL [and RfR]).
    /// PTA is calculated according to formula (Avg500Hz + Avg1kHz + Avg2kHz)/3
    /// In the unlikely event that a frequency is missing, PTA is NULL.
    /// </summary>
    /// <param name="audiogram">The audiogram.</param>
    /// <returns></returns>
    public static double? CalculatePtaFletcher(IToneAudiogram audiogram, out Dictionary<TToneAvgFrequencies, short> frequenciesUsedForCalculation)
    {
      // Assigned first because the out parameter must be set on every early return.
      frequenciesUsedForCalculation = null;
      if (audiogram == null)
        return null;

      if (audiogram.Curve == null)
        return null;

      var dataDictionary = new Dictionary<TToneAvgFrequencies, short>();

      foreach (var freq in Enum.GetValues(typeof(TToneAvgFrequencies)).Cast<TToneAvgFrequencies>().Where(x => x == TToneAvgFrequencies.FREQ_500 || x == TToneAvgFrequencies.FREQ_1000 || x == TToneAvgFrequencies.FREQ_2000).ToList())
      {
        var freqAsInt = (int)freq;

        if (freqAsInt <= 0)
          continue;

        ITonePoint tonePoint;
        if (!audiogram.CurvePoints.TryGetValue(freqAsInt, out tonePoint))
        {
          return null;
        }

        if (tonePoint.IsUndefined || tonePoint.Intensity1 == -32767 ||
          (tonePoint.Status != TPointStatus.PT_PT && tonePoint.Status != TPointStatus.PT_NO_RESPONSE))
        {
          return null;
        }

        dataDictionary.Add(freq, tonePoint.Intensity1);
      }

      // If any pair of the three intensities differs by more than 150, the highest intensity is
      // removed. Example: 100, 200, 400 drops the 2000 Hz point and averages (100 + 200) / 2 =
      // 150.
      if (Math.Abs(dataDictionary[TToneAvgFrequencies.FREQ_500] - dataDictionary[TToneAvgFrequencies.FREQ_1000]) > 150 ||
        Math.Abs(dataDictionary[TToneAvgFrequencies.FREQ_1000] - dataDictionary[TToneAvgFrequencies.FREQ_2000]) > 150 ||
        Math.Abs(dataDictionary[TToneAvgFrequencies.FREQ_500] - dataDictionary[TToneAvgFrequencies.FREQ_2000]) > 150)
      {
        dataDictionary.Remove(dataDictionary.OrderByDescending(kvp => kvp.Value).First().Key);
      }

      // The caller receives exactly the points that were averaged.
      frequenciesUsedForCalculation = dataDictionary;

      return dataDictionary.Average(kvp => kvp.Value);
    }
    #endregion
  }
}
