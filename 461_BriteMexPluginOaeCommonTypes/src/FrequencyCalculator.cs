/*
 * Produces F2 frequency lists between a lower and an upper bound. One overload filters a fixed
 * table chosen by a PointsPerOctave value. The other builds a geometric series whose step ratio is
 * 2^(1/pointsPerOctave). The tables are static and read-only, and each call returns a new array.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace BriteMex.Plugin.Oae.Common.Types {

  public class FrequencyCalculator {
    #region Members... 

    /// <summary>
    /// Neighbouring entries grow by a nearly constant ratio, here about 2^(1/10) ≈ 1.072, for
    /// example 500 to 536.
    /// </summary>
    static readonly double[] R_1_10_OctPerPoint = { 500, 536, 574, 616, 660, 707, 758, 812, 871, 933, 1000, 1072, 1149, 1231, 1320, 1414, 1516, 1625, 1741, 1866, 2000, 2144, 2297, 2462, 2639, 2828, 3031, 3249, 3482, 3732, 4000, 4287, 4595, 4925, 5278, 5657, 6063, 6498, 6964, 7464, 8000, 8574, 9189, 9849 };
    static readonly double[] R_1_6_OctPerPoint = { 500, 560, 625, 700, 800, 900, 1000, 1120, 1250, 1400, 1600, 1800, 2000, 2240, 2500, 2800, 3150, 3550, 4000, 4500, 5000, 5600, 6300, 7100, 8000, 9000, 10000 };
    static readonly double[] R_1_4_OctPerPoint = { 500, 595, 707, 841, 1000, 1189, 1414, 1682, 2000, 2378, 2828, 3364, 4000, 4757, 5657, 6727, 8000, 9513 };
    static readonly double[] R_1_3_OctPerPoint = { 500, 625, 800, 1000, 1250, 1600, 2000, 2500, 3150, 4000, 5000, 6300, 8000, 10000 };
    static readonly double[] R_1_2_OctPerPoint = { 500, 707, 1000, 1414, 2000, 2828, 4000, 5656, 8000 };
    static readonly double[] R_Inter_OctPerPoint = { 500, 750, 1000, 1500, 2000, 3000, 4000, 6000, 8000 };
    static readonly double[] R_1_OctPerPoint = { 500, 1000, 2000, 4000, 8000 };
    static readonly double[] R_2_OctPerPoint = { 500, 2000, 8000 };

    #endregion Definitions.... 

    #region Client functions................................................................ 

    public static double[] GetF2Frequencies(double lowerFreq, double upperFreq, PointsPerOctave pointsPerOctave) {
      double[] frequencies;
      // Only Fr_1, Fr_3, Fr_4, Fr_6 and Fr_10 have a table of their own. Any other value goes to
      // the default and uses R_Inter_OctPerPoint.
      switch (pointsPerOctave) {
        case PointsPerOctave.Fr_1:
          frequencies = R_1_OctPerPoint;
          break;
        default:
          frequencies = R_Inter_OctPerPoint;
          break;
        case PointsPerOctave.Fr_3:
          frequencies = R_1_3_OctPerPoint;
          break;
        case PointsPerOctave.Fr_4:
          frequencies = R_1_4_OctPerPoint;
          break;
        case PointsPerOctave.Fr_6:
          frequencies = R_1_6_OctPerPoint;
          break;
          case PointsPerOctave.Fr_10:
          frequencies = R_1_10_OctPerPoint;
          break;
      }

      // Both bounds are inclusive. For example, 1000 to 4000 with Fr_1 gives {1000, 2000, 4000},
      // and a lowerFreq above upperFreq gives an empty array.
      return frequencies.Where(x => x >= lowerFreq && x <= upperFreq).ToArray();
    }

    public static double[] GetF2Frequencies(double lowerFreq, double upperFreq, double pointsPerOctave,int maxNoOfPoints) {
      List<double> frequencies = new List<double>();

      double tempFreq = lowerFreq;
      double temp = Math.Round(tempFreq,1);


      double m_f2FreqRatio = Math.Pow(2, 1.0 / pointsPerOctave);

      // The unrounded tempFreq is multiplied each step so rounding errors do not add up, but the
      // bound test uses the rounded value. For example, 1000 to 2000 at 2 points per octave gives
      // 1000, 1414.2, 2000. A maxNoOfPoints of zero or less gives an empty array.
      while ((temp <= upperFreq)&&(frequencies.Count<maxNoOfPoints)) {
        frequencies.Add(temp);
        tempFreq *= m_f2FreqRatio;
        temp = Math.Round(tempFreq, 1);
      }

      return frequencies.ToArray();
    }

    #endregion //Client functions.......................................................... 
  }
}
